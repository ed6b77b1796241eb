-- The WTO database (PostgreSQL): every table and column that the model's mappings and the code's SQL name.

CREATE TABLE application_information (
    id varchar(64) PRIMARY KEY,
    preference_name varchar(255) NOT NULL,
    preference_value text
);

CREATE TABLE system_information (
    id varchar(64) PRIMARY KEY,
    build_number varchar(64),
    instance_id varchar(64),
    logged_in integer NOT NULL DEFAULT 0
);
